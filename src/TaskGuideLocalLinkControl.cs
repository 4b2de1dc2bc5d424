using System;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.TMFramework.InternalUtils.WinForms
{
	/// <summary>
	/// Task guide control for displaying local links: an optional icon and a link label whose
	/// click raises LinkClicked with the action and help topic of the link's definition.
	/// </summary>
	internal class TaskGuideLocalLinkControl : System.Windows.Forms.UserControl
	{
		private System.Drawing.Graphics m_graphics;
		private System.Windows.Forms.PictureBox pictureBox;
		private System.Windows.Forms.LinkLabel linkLabel;
		private string toolTipText = string.Empty;
		private string m_linkAction;
		private string m_helpTopic = "";
		private HelpType m_helpContext;
		private TaskGuideRule[] m_rules;
		private bool[] m_matches;

		internal TaskGuideLocalLinkControl()
		{
			InitializeComponent();
			linkLabel.Text = string.Empty;
			pictureBox.Visible = false;
		}

		private void InitializeComponent()
		{
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.linkLabel = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// pictureBox
			// 
			this.pictureBox.Location = new System.Drawing.Point(0, 0);
			this.pictureBox.Name = "m_pictureBox";
			this.pictureBox.Size = new System.Drawing.Size(24, 24);
			this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox.TabIndex = 0;
			this.pictureBox.TabStop = false;
			this.pictureBox.Click += new System.EventHandler(this.PictureBox_Click);
			// 
			// linkLabel
			// 
			this.linkLabel.ActiveLinkColor = System.Drawing.Color.BlueViolet;
			this.linkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.linkLabel.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.linkLabel.LinkColor = System.Drawing.Color.Blue;
			this.linkLabel.Location = new System.Drawing.Point(32, 0);
			this.linkLabel.Name = "m_linkLabel";
			this.linkLabel.Size = new System.Drawing.Size(176, 24);
			this.linkLabel.TabIndex = 1;
			this.linkLabel.TabStop = true;
			this.linkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.linkLabel.UseMnemonic = false;
			this.linkLabel.VisitedLinkColor = System.Drawing.Color.Blue;
			this.linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabel_LinkClicked);
			// 
			// TaskGuideLocalLinkControl
			// 
			this.Controls.Add(this.linkLabel);
			this.Controls.Add(this.pictureBox);
			this.Name = "TaskGuideLocalLinkControl";
			this.Size = new System.Drawing.Size(208, 24);
			this.ResumeLayout(false);
		}

		#region Properties
		public string ToolTipText
		{
			get { return toolTipText; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("ToolTipText");
				toolTipText = value;
			}
		}

		/// <summary>
		/// All three link colors are set together, as on the URL link.
		/// </summary>
		public override Color ForeColor
		{
			get { return linkLabel.LinkColor; }
			set
			{
				linkLabel.LinkColor = value;
				linkLabel.ActiveLinkColor = value;
				linkLabel.VisitedLinkColor = value;
			}
		}

		public string Action
		{
			get { return m_linkAction; }
		}

		public string HelpTopic
		{
			get { return m_helpTopic; }
		}

		public HelpType HelpKind
		{
			get { return m_helpContext; }
		}

		public new bool AutoSize
		{
			get { return linkLabel.AutoSize; }
			set { linkLabel.AutoSize = value; }
		}

		/// <summary>
		/// The height that shows the wrapped text, at least the icon's height.
		/// </summary>
		public int RecommendedHeight
		{
			get
			{
				if (m_graphics == null)
					m_graphics = CreateGraphics();
				if (linkLabel.Width <= 0)
					return 0;
				int pictureBoxHeight = pictureBox.Height;
				SizeF s = m_graphics.MeasureString(linkLabel.Text, linkLabel.Font,
					(SizeF)new Size(linkLabel.Width, 10000));
				int nHeight = s.ToSize().Height;
				if (nHeight < pictureBoxHeight)
				{
					nHeight = pictureBoxHeight;
					linkLabel.TextAlign = ContentAlignment.MiddleLeft;
				}
				else
				{
					linkLabel.TextAlign = ContentAlignment.TopLeft;
				}
				return nHeight;
			}
		}
		#endregion

		#region Worker functions
		/// <summary>
		/// All rules must hold; only the rules named like the item are re-evaluated, the others
		/// keep their last result.
		/// </summary>
		internal bool Matches(TaskGuideStateItem item)
		{
			if (m_rules == null)
				return true;

			bool isAllMatched = true;
			for (int i = 0; i < m_rules.Length; i++)
			{
				if (object.Equals(m_rules[i].Name, item.Name))
				{
					m_matches[i] = m_rules[i].Matches(item.Value);
				}
				if (!m_matches[i])
				{
					isAllMatched = false;
				}
			}
			return isAllMatched;
		}

		private void SetRules(string ruleString)
		{
			string[] ruleStrings = ruleString.Split(new char[] {','});
			m_rules = new TaskGuideRule[ruleStrings.Length];
			m_matches = new bool[ruleStrings.Length];
			for (int i = 0; i < ruleStrings.Length; i++)
			{
				m_rules[i] = new TaskGuideRule(ruleStrings[i]);
				m_matches[i] = true;
			}
		}

		/// <summary>
		/// Define one instance of a local link to display
		/// </summary>
		internal void Define(LocalLinkType definition, ImageList imageList, string[] imageNames)
		{
			linkLabel.Text = string.Empty;
			toolTipText = string.Empty;
			if (definition.LinkText != null)
			{
				linkLabel.Text = definition.LinkText;
			}
			m_linkAction = string.Empty;
			if (definition.Action.actionName != null)
			{
				m_linkAction = definition.Action.actionName;
			}
			if (definition.Action.helpTopic != null)
			{
				m_helpTopic = definition.Action.helpTopic;
			}
			if (definition.Action.showHelpContextSpecified)
			{
				m_helpContext = definition.Action.showHelpContext;
			}
			pictureBox.Visible = false;
			if (definition.iconSpecified && imageList != null && imageNames != null)
			{
				int iIndex = Array.FindIndex(imageNames, delegate(string name) { return name.Trim().Equals(definition.icon.Trim()); });
				if (iIndex >= 0 && iIndex < imageList.Images.Count)
				{
					Image image = imageList.Images[iIndex];
					// Images up to 24x24 are centered unscaled, larger ones are stretched.
					pictureBox.SizeMode = (image.Height > 24 || image.Width > 24) ?
						PictureBoxSizeMode.StretchImage : PictureBoxSizeMode.CenterImage;
					pictureBox.Image = image;
					pictureBox.Visible = true;
				}
			}
			if (definition.LinkTip != null && definition.LinkTip.Length > 0)
			{
				toolTipText = definition.LinkTip;
			}
			SetRules(definition.Action.selectWhen != null ? definition.Action.selectWhen : string.Empty);
		}
		#endregion

		#region Events
		protected virtual void OnLinkClicked(EventArgs e)
		{
			if (this.LinkClicked != null)
				LinkClicked(this, e);
		}

		private void PictureBox_Click(object sender, System.EventArgs e)
		{
			// Clicks on the icon and on the label both raise the same LinkClicked event.
			OnLinkClicked(new EventArgs());
		}

		private void LinkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			OnLinkClicked(new EventArgs());
		}

		/// <summary>
		/// LinkClicked is fired when the link label or its icon has been clicked
		/// </summary>
		public event System.EventHandler LinkClicked;
		#endregion
	}
}
