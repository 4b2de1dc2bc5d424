/*
 * Modal dialog that lists the page names passed in as a string array and reports which one the
 * user picked. The OK and Cancel buttons carry DialogResult values and are the form's accept and
 * cancel buttons, so pressing either closes the dialog with that result, and double-clicking the
 * list presses OK. After the dialog closes, the caller reads the choice from SelectedPage.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Agilent.TMFramework.InternalUtils.WinForms
{
	/// <summary>
	/// Implements a page selection dialog
	/// </summary>
	internal class TaskGuidePageSelectionDialog : System.Windows.Forms.Form
	{
		public TaskGuidePageSelectionDialog(String[] pagesAvailable)
		{
			// The check runs before InitializeComponent, so a null list fails before any controls
			// are created. An empty array is accepted and shows an empty list.
			if(pagesAvailable == null)
			{
				throw new ArgumentNullException("pagesAvailable");
			}
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			//
			//Initializes the page selection list box.
			m_availablePagesList.DataSource = pagesAvailable;
			//
			//Setup the size constraints on the active form.
			m_height = this.Height;
			m_width = this.Width;
			

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if ( components != null ) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            global::System.Resources.ResourceManager resources = new global::System.Resources.ResourceManager(typeof(TaskGuidePageSelectionDialog));
			this.m_availablePagesList = new System.Windows.Forms.ListBox();
			this.m_selectPagesLabel = new System.Windows.Forms.Label();
			this.m_okButton = new System.Windows.Forms.Button();
			this.m_cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_availablePagesList
			// 
            this.m_availablePagesList.AccessibleDescription = resources.GetString("m_availablePagesList.AccessibleDescription");
            this.m_availablePagesList.AccessibleName = resources.GetString("m_availablePagesList.AccessibleName");
            this.m_availablePagesList.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_availablePagesList.Anchor")));
            this.m_availablePagesList.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_availablePagesList.BackgroundImage")));
            this.m_availablePagesList.ColumnWidth = ((int)(resources.GetObject("m_availablePagesList.ColumnWidth")));
            this.m_availablePagesList.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_availablePagesList.Dock")));
            this.m_availablePagesList.Enabled = ((bool)(resources.GetObject("m_availablePagesList.Enabled")));
            this.m_availablePagesList.Font = ((System.Drawing.Font)(resources.GetObject("m_availablePagesList.Font")));
            this.m_availablePagesList.HorizontalExtent = ((int)(resources.GetObject("m_availablePagesList.HorizontalExtent")));
            this.m_availablePagesList.HorizontalScrollbar = ((bool)(resources.GetObject("m_availablePagesList.HorizontalScrollbar")));
            this.m_availablePagesList.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_availablePagesList.ImeMode")));
            this.m_availablePagesList.IntegralHeight = ((bool)(resources.GetObject("m_availablePagesList.IntegralHeight")));
            this.m_availablePagesList.ItemHeight = ((int)(resources.GetObject("m_availablePagesList.ItemHeight")));
            this.m_availablePagesList.Location = ((System.Drawing.Point)(resources.GetObject("m_availablePagesList.Location")));
			this.m_availablePagesList.Name = "m_availablePagesList";
            this.m_availablePagesList.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_availablePagesList.RightToLeft")));
            this.m_availablePagesList.ScrollAlwaysVisible = ((bool)(resources.GetObject("m_availablePagesList.ScrollAlwaysVisible")));
            this.m_availablePagesList.Size = ((System.Drawing.Size)(resources.GetObject("m_availablePagesList.Size")));
            this.m_availablePagesList.TabIndex = ((int)(resources.GetObject("m_availablePagesList.TabIndex")));
            this.m_availablePagesList.Visible = ((bool)(resources.GetObject("m_availablePagesList.Visible")));
            this.m_availablePagesList.DoubleClick += new System.EventHandler(this.m_availablePagesList_DoubleClick);
			// 
			// m_selectPagesLabel
			// 
            this.m_selectPagesLabel.AccessibleDescription = resources.GetString("m_selectPagesLabel.AccessibleDescription");
            this.m_selectPagesLabel.AccessibleName = resources.GetString("m_selectPagesLabel.AccessibleName");
            this.m_selectPagesLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_selectPagesLabel.Anchor")));
            this.m_selectPagesLabel.AutoSize = ((bool)(resources.GetObject("m_selectPagesLabel.AutoSize")));
            this.m_selectPagesLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_selectPagesLabel.Dock")));
            this.m_selectPagesLabel.Enabled = ((bool)(resources.GetObject("m_selectPagesLabel.Enabled")));
            this.m_selectPagesLabel.Font = ((System.Drawing.Font)(resources.GetObject("m_selectPagesLabel.Font")));
            this.m_selectPagesLabel.Image = ((System.Drawing.Image)(resources.GetObject("m_selectPagesLabel.Image")));
            this.m_selectPagesLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_selectPagesLabel.ImageAlign")));
            this.m_selectPagesLabel.ImageIndex = ((int)(resources.GetObject("m_selectPagesLabel.ImageIndex")));
            this.m_selectPagesLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_selectPagesLabel.ImeMode")));
            this.m_selectPagesLabel.Location = ((System.Drawing.Point)(resources.GetObject("m_selectPagesLabel.Location")));
			this.m_selectPagesLabel.Name = "m_selectPagesLabel";
            this.m_selectPagesLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_selectPagesLabel.RightToLeft")));
            this.m_selectPagesLabel.Size = ((System.Drawing.Size)(resources.GetObject("m_selectPagesLabel.Size")));
            this.m_selectPagesLabel.TabIndex = ((int)(resources.GetObject("m_selectPagesLabel.TabIndex")));
            this.m_selectPagesLabel.Text = resources.GetString("m_selectPagesLabel.Text");
            this.m_selectPagesLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_selectPagesLabel.TextAlign")));
            this.m_selectPagesLabel.Visible = ((bool)(resources.GetObject("m_selectPagesLabel.Visible")));
			// 
			// m_okButton
			// 
            this.m_okButton.AccessibleDescription = resources.GetString("m_okButton.AccessibleDescription");
            this.m_okButton.AccessibleName = resources.GetString("m_okButton.AccessibleName");
            this.m_okButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_okButton.Anchor")));
            this.m_okButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_okButton.BackgroundImage")));
			this.m_okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_okButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_okButton.Dock")));
            this.m_okButton.Enabled = ((bool)(resources.GetObject("m_okButton.Enabled")));
            this.m_okButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_okButton.FlatStyle")));
            this.m_okButton.Font = ((System.Drawing.Font)(resources.GetObject("m_okButton.Font")));
            this.m_okButton.Image = ((System.Drawing.Image)(resources.GetObject("m_okButton.Image")));
            this.m_okButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_okButton.ImageAlign")));
            this.m_okButton.ImageIndex = ((int)(resources.GetObject("m_okButton.ImageIndex")));
            this.m_okButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_okButton.ImeMode")));
            this.m_okButton.Location = ((System.Drawing.Point)(resources.GetObject("m_okButton.Location")));
			this.m_okButton.Name = "m_okButton";
            this.m_okButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_okButton.RightToLeft")));
            this.m_okButton.Size = ((System.Drawing.Size)(resources.GetObject("m_okButton.Size")));
            this.m_okButton.TabIndex = ((int)(resources.GetObject("m_okButton.TabIndex")));
            this.m_okButton.Text = resources.GetString("m_okButton.Text");
            this.m_okButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_okButton.TextAlign")));
            this.m_okButton.Visible = ((bool)(resources.GetObject("m_okButton.Visible")));
			// 
			// m_cancelButton
			// 
            this.m_cancelButton.AccessibleDescription = resources.GetString("m_cancelButton.AccessibleDescription");
            this.m_cancelButton.AccessibleName = resources.GetString("m_cancelButton.AccessibleName");
            this.m_cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_cancelButton.Anchor")));
            this.m_cancelButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_cancelButton.BackgroundImage")));
			this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cancelButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_cancelButton.Dock")));
            this.m_cancelButton.Enabled = ((bool)(resources.GetObject("m_cancelButton.Enabled")));
            this.m_cancelButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_cancelButton.FlatStyle")));
            this.m_cancelButton.Font = ((System.Drawing.Font)(resources.GetObject("m_cancelButton.Font")));
            this.m_cancelButton.Image = ((System.Drawing.Image)(resources.GetObject("m_cancelButton.Image")));
            this.m_cancelButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_cancelButton.ImageAlign")));
            this.m_cancelButton.ImageIndex = ((int)(resources.GetObject("m_cancelButton.ImageIndex")));
            this.m_cancelButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_cancelButton.ImeMode")));
            this.m_cancelButton.Location = ((System.Drawing.Point)(resources.GetObject("m_cancelButton.Location")));
			this.m_cancelButton.Name = "m_cancelButton";
            this.m_cancelButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_cancelButton.RightToLeft")));
            this.m_cancelButton.Size = ((System.Drawing.Size)(resources.GetObject("m_cancelButton.Size")));
            this.m_cancelButton.TabIndex = ((int)(resources.GetObject("m_cancelButton.TabIndex")));
            this.m_cancelButton.Text = resources.GetString("m_cancelButton.Text");
            this.m_cancelButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_cancelButton.TextAlign")));
            this.m_cancelButton.Visible = ((bool)(resources.GetObject("m_cancelButton.Visible")));
			// 
			// TaskGuidePageSelectionDialog
			// 
			this.AcceptButton = this.m_okButton;
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CancelButton = this.m_cancelButton;
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.m_cancelButton);
			this.Controls.Add(this.m_okButton);
			this.Controls.Add(this.m_selectPagesLabel);
			this.Controls.Add(this.m_availablePagesList);
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
            this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
            this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "TaskGuidePageSelectionDialog";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
            this.Text = resources.GetString("$this.Text");
			this.ResumeLayout(false);

		}
		#endregion

		#region Display handling
		private void m_availablePagesList_DoubleClick(object sender, System.EventArgs e)
		{
			// A double-click on blank space below the items also presses OK, so SelectedPage can
			// then return an empty string.
			m_okButton.PerformClick();
		}

		public String SelectedPage
		{
			get
			{
				// Both the no-selection case and a null item give an empty string rather than
				// null.
				if(m_availablePagesList.SelectedIndex == -1)
					return "";
				else
					if(m_availablePagesList.SelectedItem == null)
						return "";
					else
						return m_availablePagesList.SelectedItem as String;
			}
		}
		#endregion

		#region Member Variables
		private int m_height;
		private int m_width;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ListBox m_availablePagesList;
		private System.Windows.Forms.Label m_selectPagesLabel;
		private System.Windows.Forms.Button m_okButton;
		private System.Windows.Forms.Button m_cancelButton;
		#endregion Member Variables
	}
}
